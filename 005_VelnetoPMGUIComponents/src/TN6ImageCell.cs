/*
 * Renders one picture as a fixed-layout WinForms cell with a filename and ID, a selection icon,
 * quantity up/down buttons, a product text field, and edits, rotate or video-extract buttons, and
 * reports user actions through events. Public properties store their value in a field and then
 * push it to the child controls, mostly by calling ExpandedStateChanged or SetQuantityControls.
 * ExpandedStateChanged recomputes each child's visibility from the expanded, toggle, video,
 * minimized and visibility flags. SetQuantityControls refreshes the quantity text, the button
 * enablement and the selection icon. Both end in UpdateProductInfoField, so the product text
 * follows quantity and mode changes made through these properties. Quantity and MaximumQuantity
 * share one clamp rule in which -1 means no maximum, and the four click and touch events are
 * suppressed while Selectable is false, while a WinForms timer created on demand and disposed on
 * hide blinks the please-wait label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Device;
using Velneto.PM.AppObjects;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Imaging.ImageObjects;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// A batch selection Image Cell that has quantity controls, on-image edit button, etc.
    /// </summary>
    public class TN6ImageCell : KioskUserControlBase, ITopLevelKioskWindow, IBatchSelectionImageCell3, IBatchSelectionImageCell2, IBatchSelectionImageCell, IBatchSelectionImageCell4, IBatchSelectionImageCell5
    {
        // Used for blinking, designed to appear like a blinking cursor
        protected int INITIAL_DELAY = 1000;
        /// <summary>
        /// The tick handler switches the timer from INITIAL_DELAY to this value on its first tick.
        /// The label therefore first appears after 1000 ms and then toggles every 250 ms.
        /// </summary>
        protected int BLINK_DELAY = 250;

        #region Private Properties

        #region Internal UI Components

        /// <summary>
        /// Lowest control in the z-order and the same size as the cell. ExpandedStateChanged
        /// resizes it to its loaded bitmap and then resizes the whole cell to match.
        /// </summary>
        private ImageBox imageBoxBackground;
        /// <summary>
        /// The cell starts expanded, so the Expanded setter's equality check skips a relayout when
        /// the first value set is true.
        /// </summary>
        private bool _expanded = true;
        /// <summary>
        /// Kept in step with textFieldQuantity and the selection icon only through
        /// SetQuantityControls, so change it through Quantity or MaximumQuantity rather than
        /// directly.
        /// </summary>
        private int _quantity = 0;
        /// <summary>
        /// -1 means no upper bound. Any other value caps Quantity and disables the up button once
        /// it is reached.
        /// </summary>
        private int _maximumQuantity = -1;
        /// <summary>
        /// Applied to the edits button only while expanded and not minimized.
        /// </summary>
        private bool _editsVisible = true;

        private bool _pictureVisible = true;
        private bool _warningVisible = false;
        private bool _quantityControlsVisible = true;
        /// <summary>
        /// Gates the edits button, the selection box and the warning glyph, and stops the Raise
        /// methods for edits, extract, rotate and touch from firing.
        /// </summary>
        private bool _selectable = true;

        /// <summary>
        /// Used as the background key while expanded, unless the selection is minimized.
        /// </summary>
        private string _expandedBackgroundDatabaseKey = "TN6ImageCell.ExpandedBackground";
        private string _regularBackgroundDatabaseKey = "TN6ImageCell.RegularBackground";

        /// <summary>
        /// The selection box shows this key when the quantity is above zero and the NotSelected key
        /// otherwise.
        /// </summary>
        private string _selectionIconSelectedDatabaseKey = "TN6ImageCell.SelectedIcon";
        private string _selectionIconNotSelectedDatabaseKey = "TN6ImageCell.UnselectedIcon";

        private string _warningGlyphDatabaseKey = "TN6ImageCell.WarningGlyph";

        private string _quantityTextFieldDatabaseKey = "TN6ImageCell.QuantityFieldBackground";
        private string _productTextFieldDatabaseKey = "TN6ImageCell.ProductFieldbackground";

        /// <summary>
        /// Text key passed to MediaSupport.GetTextString, not the displayed text itself.
        /// </summary>
        private string _productInfo = "4x6";

        private string _editsButtonDatabaseKey = "TN6ImageCell.EditsEnlargements";
        private string _editsButtonLabelDatabaseKey = "TN6ImageCell.EditsEnlargements";

        /// <summary>
        /// In toggle mode the quantity controls and product field are hidden, and the rotate button
        /// and its label are shown instead.
        /// </summary>
        private bool _toggleMode = false;
        private bool _useAlternateProductText = false;
        private string _alternateProductText = "";

        private ImageBox imageBoxSelectionBox;

        private ImageBox imageBoxWarning;
        private TextField textFieldQuantity;
        private TextField textFieldProduct;

        private ImageButton imageButtonQuantityUp;
        private ImageButton imageButtonQuantityDown;
        private ImageButton imageButtonEdits;
        private ImageButton imageButtonRotate;
        private TransparentLabel transparentLabelEdits;
        private TransparentLabel transparentLabelFilename;
        private TransparentLabel transparentLabelID;

        /// <summary>
        /// Null whenever no please-wait blink is running. ShowPleaseWaitNotification creates it,
        /// and HidePleaseWaitNotification and Dispose clear it.
        /// </summary>
        private Timer _pleaseWaitTimer;
        private TransparentLabel transparentLabelPleaseWait;
        private TransparentLabel transparentLabelRotate;
        private Container components = null;
        /// <summary>
        /// Stored for the owner and not read by this control.
        /// </summary>
        private int _cellIndex = 0;

        /// <summary>
        /// When true in expanded mode, the background is left as it is and all quantity, product,
        /// edits and rotate controls are hidden.
        /// </summary>
        private bool _minimizedSelection;
        #endregion

        #region Video Components
        /// <summary>
        /// Read by ExpandedStateChanged to swap the edits label for the extract controls and to
        /// hide the quantity controls.
        /// </summary>
        private bool _videoMode;
        /// <summary>
        /// Combined with Selectable for the selection box's visibility in the Selectable setter.
        /// </summary>
        private bool _videoSelectable = true;

        private TransparentLabel transparentLabelExtractVideo;
        private ImageButton imageButtonExtractVideo;
        private ImageBox imageBoxVideoGlyph;

        private bool _showProductLabel = true;
        private bool _showVideoTimeLabel = true;
        private bool _showVideoGlyph = true;
        /// <summary>
        /// Quantity that the first up press jumps to from zero. It is also the floor below which a
        /// down press drops straight to zero.
        /// </summary>
        private int _initialQuantity = 1;
        /// <summary>
        /// Step added or removed by each up or down press, including each auto-repeat.
        /// </summary>
        private int _incrementQuantity = 1;
        private TextField textFieldVideoTime;
        /// <summary>
        /// Source of ImageChanged for the label refresh, and one of the many controls whose clicks
        /// are routed to imaViewer_Click.
        /// </summary>
        private ImaViewer imaViewer;
        #endregion

        #endregion

        #region Event Declarations

        /// <summary>
        /// Raised with null EventArgs on every quantity button release, at the maximum, at zero,
        /// and when a clamp lowers the quantity.
        /// </summary>
        public event EventHandler QuantityChanged;
        public event EventHandler EditsButtonClicked;
        public event EventHandler ExtractVideoButtonClicked;
        public event EventHandler RotateButtonClicked;
        /// <summary>
        /// Raised from a click or double-click on most child controls, but not from the quantity,
        /// edits, rotate or extract buttons.
        /// </summary>
        public event EventHandler ImageCellTouched;
        #endregion

        #region Constructor/Dispose

        /// <summary>
        /// Default ctor
        /// </summary>
        public TN6ImageCell()
        {
            // Required by the Designer
            InitializeComponent();

            // The display starts at zero to match _quantity. SetQuantityControls is not run here,
            // so the button enablement and selection icon keep their designer state until Quantity
            // or MaximumQuantity is first set.
            textFieldQuantity.Text = "0";
            textFieldProduct.Text = "";

            // hook up label changing event when image is changed
            imaViewer.ImageChanged += imageBoxSelectionBox.UnderlyingImageChangedHandler;
            // Dispose removes exactly these three ImageChanged subscriptions, so keep both lists
            // in step.
            imaViewer.ImageChanged += transparentLabelFilename.UnderlyingImageChangedHandler;
            imaViewer.ImageChanged += transparentLabelID.UnderlyingImageChangedHandler;
        }

        /// <summary>
        /// Dispose code
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // On the disposing path the timer is stopped and released first so no Tick arrives
            // during teardown. After that, the handlers wired in the constructor and
            // InitializeComponent are detached.
            if (disposing)
            {
                try
                {
                    if (_pleaseWaitTimer != null)
                    {
                        _pleaseWaitTimer.Tick -= new EventHandler(_pleaseWaitTimer_Tick);
                        _pleaseWaitTimer.Stop();
                        _pleaseWaitTimer.Dispose();
                        _pleaseWaitTimer = null;
                    }
                }
                catch (System.NullReferenceException)
                {
                    // Do nothing. It doesn't matter. We are disposing
                }

                // Mirrors the three subscriptions added in the constructor.
                imaViewer.ImageChanged -= imageBoxSelectionBox.UnderlyingImageChangedHandler;
                imaViewer.ImageChanged -= transparentLabelFilename.UnderlyingImageChangedHandler;
                imaViewer.ImageChanged -= transparentLabelID.UnderlyingImageChangedHandler;

                // Detaches the click and double-click routing that sends touches on the
                // background, icons, fields and labels to imaViewer_Click.
                this.imageBoxBackground.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.imageBoxBackground.Click -= new EventHandler(this.imaViewer_Click);
                this.imageBoxSelectionBox.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.imageBoxSelectionBox.Click -= new EventHandler(this.imaViewer_Click);
                this.imageBoxWarning.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.imageBoxWarning.Click -= new EventHandler(this.imaViewer_Click);

                this.textFieldQuantity.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.textFieldQuantity.Click -= new EventHandler(this.imaViewer_Click);

                this.textFieldProduct.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.textFieldProduct.Click -= new EventHandler(this.imaViewer_Click);

                // The up button's Click and AutoClick both go to the same handler, so both are
                // removed along with MouseUp.
                this.imageButtonQuantityUp.Click -= new EventHandler(this.imageButtonQuantityUp_Click);
                this.imageButtonQuantityUp.AutoClick -= new EventHandler(this.imageButtonQuantityUp_Click);
                this.imageButtonQuantityUp.MouseUp -= new MouseEventHandler(this.imageButtonQuantityUp_MouseUp);

                this.imageButtonQuantityDown.Click -= new EventHandler(this.imageButtonQuantityDown_Click);
                this.imageButtonQuantityDown.AutoClick -= new EventHandler(this.imageButtonQuantityDown_Click);
                this.imageButtonQuantityDown.MouseUp -= new MouseEventHandler(this.imageButtonQuantityDown_MouseUp);

                this.imageButtonEdits.Click -= new EventHandler(this.imageButtonEdits_Click);

                this.transparentLabelEdits.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.transparentLabelEdits.Click -= new EventHandler(this.imaViewer_Click);

                this.transparentLabelFilename.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.transparentLabelFilename.Click -= new EventHandler(this.imaViewer_Click);

                this.transparentLabelID.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.transparentLabelID.Click -= new EventHandler(this.imaViewer_Click);

                this.imaViewer.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.imaViewer.Click -= new EventHandler(this.imaViewer_Click);

                this.transparentLabelPleaseWait.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.transparentLabelPleaseWait.Click -= new EventHandler(this.imaViewer_Click);

                this.imageButtonExtractVideo.Click -= new EventHandler(this.imageButtonExtractVideo_Click);

                this.imageBoxVideoGlyph.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.imageBoxVideoGlyph.Click -= new EventHandler(this.imaViewer_Click);


                this.textFieldVideoTime.DoubleClick -= new EventHandler(this.imaViewer_Click);
                this.textFieldVideoTime.Click -= new EventHandler(this.imaViewer_Click);

                // The container is disposed only when one exists.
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
            this.imageBoxBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.imageBoxSelectionBox = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.imageBoxWarning = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.textFieldQuantity = new Velneto.RetailPlatform.Gui.WinForm.TextField();
            this.textFieldProduct = new Velneto.RetailPlatform.Gui.WinForm.TextField();
            this.imageButtonQuantityUp = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.imageButtonQuantityDown = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.imageButtonEdits = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.imageButtonRotate = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.transparentLabelEdits = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentLabelFilename = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentLabelID = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imaViewer = new Velneto.RetailPlatform.Gui.WinForm.ImaViewer();
            this.transparentLabelPleaseWait = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentLabelRotate = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentLabelExtractVideo = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imageButtonExtractVideo = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.imageBoxVideoGlyph = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.textFieldVideoTime = new Velneto.RetailPlatform.Gui.WinForm.TextField();
            this.SuspendLayout();
            // 
            // imageBoxBackground
            // 
            this.imageBoxBackground.DatabaseKey = "TN6ImageCell.ExpandedBackground";
            this.imageBoxBackground.Location = new System.Drawing.Point(0, 0);
            this.imageBoxBackground.Name = "imageBoxBackground";
            this.imageBoxBackground.Size = new System.Drawing.Size(214, 342);
            this.imageBoxBackground.TabIndex = 0;
            this.imageBoxBackground.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxBackground.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageBoxSelectionBox
            // 
            this.imageBoxSelectionBox.DatabaseKey = "TN6ImageCell.UnSelectedIcon";
            this.imageBoxSelectionBox.Location = new System.Drawing.Point(9, 8);
            this.imageBoxSelectionBox.Name = "imageBoxSelectionBox";
            this.imageBoxSelectionBox.Size = new System.Drawing.Size(22, 21);
            this.imageBoxSelectionBox.TabIndex = 1;
            this.imageBoxSelectionBox.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxSelectionBox.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageBoxWarning
            // 
            this.imageBoxWarning.DatabaseKey = "TN6ImageCell.WarningGlyph";
            this.imageBoxWarning.Location = new System.Drawing.Point(182, 178);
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
            this.textFieldQuantity.Location = new System.Drawing.Point(18, 270);
            this.textFieldQuantity.Name = "textFieldQuantity";
            this.textFieldQuantity.Size = new System.Drawing.Size(83, 22);
            this.textFieldQuantity.TabIndex = 3;
            this.textFieldQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.textFieldQuantity.TextAlignLocked = false;
            this.textFieldQuantity.TextColorKey = "ImageCell.Quantity";
            this.textFieldQuantity.TextDatabaseKey = "";
            this.textFieldQuantity.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.textFieldQuantity.TextMargin = 5;
            this.textFieldQuantity.TextOpacity = ((byte)(255));
            this.textFieldQuantity.TextTrimming = System.Drawing.StringTrimming.Word;
            this.textFieldQuantity.TextUseParentText = true;
            this.textFieldQuantity.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.textFieldQuantity.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // textFieldProduct
            // 
            this.textFieldProduct.DatabaseKey = "TN6ImageCell.QuantityFieldBackground";
            this.textFieldProduct.ForeColor = System.Drawing.Color.White;
            this.textFieldProduct.Location = new System.Drawing.Point(12, 202);
            this.textFieldProduct.Name = "textFieldProduct";
            this.textFieldProduct.Size = new System.Drawing.Size(192, 22);
            this.textFieldProduct.TabIndex = 4;
            this.textFieldProduct.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.textFieldProduct.TextAlignLocked = false;
            this.textFieldProduct.TextColorKey = "ImageCell.Product";
            this.textFieldProduct.TextDatabaseKey = null;
            this.textFieldProduct.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.textFieldProduct.TextMargin = 5;
            this.textFieldProduct.TextOpacity = ((byte)(255));
            this.textFieldProduct.TextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.textFieldProduct.TextUseParentText = true;
            this.textFieldProduct.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.textFieldProduct.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageButtonQuantityUp
            // 
            this.imageButtonQuantityUp.AutoClickEnabled = true;
            this.imageButtonQuantityUp.AutoClicksPerSecond = 10;
            this.imageButtonQuantityUp.DatabaseKey = "TN6ImageCell.QuantityUp";
            this.imageButtonQuantityUp.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonQuantityUp.Hilighted = false;
            this.imageButtonQuantityUp.IdentifierForControl = null;
            this.imageButtonQuantityUp.Location = new System.Drawing.Point(22, 225);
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
            this.imageButtonQuantityUp.TextOpacity = ((byte)(255));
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
            this.imageButtonQuantityDown.AutoClicksPerSecond = 10;
            this.imageButtonQuantityDown.DatabaseKey = "TN6ImageCell.QuantityDown";
            this.imageButtonQuantityDown.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonQuantityDown.Hilighted = false;
            this.imageButtonQuantityDown.IdentifierForControl = null;
            this.imageButtonQuantityDown.Location = new System.Drawing.Point(22, 290);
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
            this.imageButtonQuantityDown.TextOpacity = ((byte)(255));
            this.imageButtonQuantityDown.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonQuantityDown.TextUseParentText = false;
            this.imageButtonQuantityDown.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonQuantityDown.Click += new System.EventHandler(this.imageButtonQuantityDown_Click);
            this.imageButtonQuantityDown.AutoClick += new System.EventHandler(this.imageButtonQuantityDown_Click);
            this.imageButtonQuantityDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.imageButtonQuantityDown_MouseUp);
            // 
            // imageButtonEdits
            // 
            this.imageButtonEdits.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.StandardButton;
            this.imageButtonEdits.DatabaseKey = "TN6ImageCell.EditsEnlargements";
            this.imageButtonEdits.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonEdits.Hilighted = false;
            this.imageButtonEdits.IdentifierForControl = null;
            this.imageButtonEdits.Location = new System.Drawing.Point(117, 226);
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
            // imageButtonRotate
            // 
            this.imageButtonRotate.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.StandardButton;
            this.imageButtonRotate.DatabaseKey = "Edit.Rotate";
            this.imageButtonRotate.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonRotate.Hilighted = false;
            this.imageButtonRotate.IdentifierForControl = null;
            this.imageButtonRotate.Location = new System.Drawing.Point(14, 226);
            this.imageButtonRotate.Name = "imageButtonRotate";
            this.imageButtonRotate.Size = new System.Drawing.Size(79, 79);
            this.imageButtonRotate.StaticContentControl = true;
            this.imageButtonRotate.TabIndex = 7;
            this.imageButtonRotate.Text = "imageButtonRotate";
            this.imageButtonRotate.TextAlignLocked = false;
            this.imageButtonRotate.TextColorKey = null;
            this.imageButtonRotate.TextDatabaseKey = null;
            this.imageButtonRotate.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonRotate.TextMargin = 0;
            this.imageButtonRotate.TextOpacity = ((byte)(255));
            this.imageButtonRotate.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonRotate.TextUseParentText = false;
            this.imageButtonRotate.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonRotate.Click += new System.EventHandler(this.imageButtonRotate_Click);
            // 
            // transparentLabelEdits
            // 
            this.transparentLabelEdits.DatabaseKey = "Edits & Enlargements";
            this.transparentLabelEdits.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelEdits.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.transparentLabelEdits.ForeColor = System.Drawing.Color.White;
            this.transparentLabelEdits.IdentifierForControl = null;
            this.transparentLabelEdits.Location = new System.Drawing.Point(100, 304);
            this.transparentLabelEdits.Name = "transparentLabelEdits";
            this.transparentLabelEdits.Size = new System.Drawing.Size(113, 35);
            this.transparentLabelEdits.StaticContentControl = true;
            this.transparentLabelEdits.TabIndex = 8;
            this.transparentLabelEdits.Text = "transparentLabel1";
            this.transparentLabelEdits.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.transparentLabelEdits.TextAlignLocked = false;
            this.transparentLabelEdits.TextColorKey = null;
            this.transparentLabelEdits.TextDatabaseKey = "Edits & Enlargements";
            this.transparentLabelEdits.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.transparentLabelEdits.TextMargin = 0;
            this.transparentLabelEdits.TextOpacity = ((byte)(255));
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
            this.transparentLabelFilename.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Status;
            this.transparentLabelFilename.ForeColor = System.Drawing.Color.White;
            this.transparentLabelFilename.IdentifierForControl = null;
            this.transparentLabelFilename.Location = new System.Drawing.Point(32, 8);
            this.transparentLabelFilename.Name = "transparentLabelFilename";
            this.transparentLabelFilename.Size = new System.Drawing.Size(136, 16);
            this.transparentLabelFilename.StaticContentControl = true;
            this.transparentLabelFilename.TabIndex = 9;
            this.transparentLabelFilename.Text = "transparentLabel1isjusttoolong!";
            this.transparentLabelFilename.TextAlignLocked = true;
            this.transparentLabelFilename.TextColorKey = "ImageCell.Filename";
            this.transparentLabelFilename.TextDatabaseKey = null;
            this.transparentLabelFilename.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Status;
            this.transparentLabelFilename.TextMargin = 0;
            this.transparentLabelFilename.TextOpacity = ((byte)(255));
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
            this.transparentLabelID.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.transparentLabelID.ForeColor = System.Drawing.Color.White;
            this.transparentLabelID.IdentifierForControl = null;
            this.transparentLabelID.Location = new System.Drawing.Point(168, 8);
            this.transparentLabelID.Name = "transparentLabelID";
            this.transparentLabelID.Size = new System.Drawing.Size(40, 16);
            this.transparentLabelID.StaticContentControl = true;
            this.transparentLabelID.TabIndex = 10;
            this.transparentLabelID.Text = "9999A";
            this.transparentLabelID.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.transparentLabelID.TextAlignLocked = true;
            this.transparentLabelID.TextColorKey = "ImageCell.ID";
            this.transparentLabelID.TextDatabaseKey = null;
            this.transparentLabelID.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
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
            this.imaViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imaViewer.ForeColor = System.Drawing.Color.White;
            this.imaViewer.Location = new System.Drawing.Point(13, 27);
            this.imaViewer.Name = "imaViewer";
            this.imaViewer.Size = new System.Drawing.Size(190, 172);
            this.imaViewer.TabIndex = 11;
            this.imaViewer.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imaViewer.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelPleaseWait
            // 
            this.transparentLabelPleaseWait.DatabaseKey = "TN6ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelPleaseWait.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Error;
            this.transparentLabelPleaseWait.ForeColor = System.Drawing.Color.White;
            this.transparentLabelPleaseWait.IdentifierForControl = null;
            this.transparentLabelPleaseWait.Location = new System.Drawing.Point(13, 27);
            this.transparentLabelPleaseWait.Name = "transparentLabelPleaseWait";
            this.transparentLabelPleaseWait.Size = new System.Drawing.Size(190, 172);
            this.transparentLabelPleaseWait.StaticContentControl = true;
            this.transparentLabelPleaseWait.TabIndex = 12;
            this.transparentLabelPleaseWait.Text = "label";
            this.transparentLabelPleaseWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transparentLabelPleaseWait.TextAlignLocked = false;
            this.transparentLabelPleaseWait.TextColorKey = "ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.TextDatabaseKey = "TN6ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Error;
            this.transparentLabelPleaseWait.TextMargin = 0;
            this.transparentLabelPleaseWait.TextOpacity = ((byte)(255));
            this.transparentLabelPleaseWait.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelPleaseWait.TextUseParentText = true;
            this.transparentLabelPleaseWait.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelPleaseWait.Visible = false;
            this.transparentLabelPleaseWait.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelPleaseWait.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelRotate
            // 
            this.transparentLabelRotate.BackColor = System.Drawing.SystemColors.Control;
            this.transparentLabelRotate.DatabaseKey = "FormBatchCustomSelect2.RotateButton";
            this.transparentLabelRotate.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelRotate.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.transparentLabelRotate.ForeColor = System.Drawing.Color.White;
            this.transparentLabelRotate.IdentifierForControl = null;
            this.transparentLabelRotate.Location = new System.Drawing.Point(8, 304);
            this.transparentLabelRotate.Name = "transparentLabelRotate";
            this.transparentLabelRotate.Size = new System.Drawing.Size(92, 30);
            this.transparentLabelRotate.StaticContentControl = true;
            this.transparentLabelRotate.TabIndex = 13;
            this.transparentLabelRotate.Text = "transparentLabelRotate";
            this.transparentLabelRotate.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.transparentLabelRotate.TextAlignLocked = false;
            this.transparentLabelRotate.TextColorKey = null;
            this.transparentLabelRotate.TextDatabaseKey = "FormBatchCustomSelect2.RotateButton";
            this.transparentLabelRotate.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.transparentLabelRotate.TextMargin = 0;
            this.transparentLabelRotate.TextOpacity = ((byte)(255));
            this.transparentLabelRotate.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelRotate.TextUseParentText = true;
            this.transparentLabelRotate.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // transparentLabelExtractVideo
            // 
            this.transparentLabelExtractVideo.DatabaseKey = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelExtractVideo.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.transparentLabelExtractVideo.ForeColor = System.Drawing.Color.White;
            this.transparentLabelExtractVideo.IdentifierForControl = null;
            this.transparentLabelExtractVideo.Location = new System.Drawing.Point(100, 302);
            this.transparentLabelExtractVideo.Name = "transparentLabelExtractVideo";
            this.transparentLabelExtractVideo.Size = new System.Drawing.Size(113, 32);
            this.transparentLabelExtractVideo.StaticContentControl = true;
            this.transparentLabelExtractVideo.TabIndex = 14;
            this.transparentLabelExtractVideo.Text = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transparentLabelExtractVideo.TextAlignLocked = true;
            this.transparentLabelExtractVideo.TextColorKey = "";
            this.transparentLabelExtractVideo.TextDatabaseKey = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.transparentLabelExtractVideo.TextMargin = 0;
            this.transparentLabelExtractVideo.TextOpacity = ((byte)(255));
            this.transparentLabelExtractVideo.TextTrimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelExtractVideo.TextUseParentText = true;
            this.transparentLabelExtractVideo.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelExtractVideo.UseMnemonic = false;
            // 
            // imageButtonExtractVideo
            // 
            this.imageButtonExtractVideo.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.StandardButton;
            this.imageButtonExtractVideo.DatabaseKey = "TN6ImageCell.ExtractVideo";
            this.imageButtonExtractVideo.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonExtractVideo.Hilighted = false;
            this.imageButtonExtractVideo.IdentifierForControl = null;
            this.imageButtonExtractVideo.Location = new System.Drawing.Point(117, 226);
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
            this.imageBoxVideoGlyph.DatabaseKey = "TN6ImageCell.VideoGlyphMedium";
            this.imageBoxVideoGlyph.Location = new System.Drawing.Point(74, 81);
            this.imageBoxVideoGlyph.Name = "imageBoxVideoGlyph";
            this.imageBoxVideoGlyph.Size = new System.Drawing.Size(62, 53);
            this.imageBoxVideoGlyph.TabIndex = 16;
            this.imageBoxVideoGlyph.Visible = false;
            this.imageBoxVideoGlyph.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxVideoGlyph.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // textFieldVideoTime
            // 
            this.textFieldVideoTime.DatabaseKey = "TN6ImageCell.QuantityFieldBackground";
            this.textFieldVideoTime.ForeColor = System.Drawing.Color.White;
            this.textFieldVideoTime.Location = new System.Drawing.Point(12, 202);
            this.textFieldVideoTime.Name = "textFieldVideoTime";
            this.textFieldVideoTime.Size = new System.Drawing.Size(192, 22);
            this.textFieldVideoTime.TabIndex = 17;
            this.textFieldVideoTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.textFieldVideoTime.TextAlignLocked = false;
            this.textFieldVideoTime.TextColorKey = "ImageCell.Quantity";
            this.textFieldVideoTime.TextDatabaseKey = "";
            this.textFieldVideoTime.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
            this.textFieldVideoTime.TextMargin = 5;
            this.textFieldVideoTime.TextOpacity = ((byte)(255));
            this.textFieldVideoTime.TextTrimming = System.Drawing.StringTrimming.Word;
            this.textFieldVideoTime.TextUseParentText = true;
            this.textFieldVideoTime.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.textFieldVideoTime.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // TN6ImageCell
            // 
            this.Controls.Add(this.textFieldVideoTime);
            this.Controls.Add(this.imageBoxVideoGlyph);
            this.Controls.Add(this.imageButtonExtractVideo);
            this.Controls.Add(this.transparentLabelExtractVideo);
            this.Controls.Add(this.transparentLabelRotate);
            this.Controls.Add(this.transparentLabelID);
            this.Controls.Add(this.transparentLabelFilename);
            this.Controls.Add(this.imageBoxWarning);
            this.Controls.Add(this.imageBoxSelectionBox);
            this.Controls.Add(this.transparentLabelPleaseWait);
            this.Controls.Add(this.imaViewer);
            this.Controls.Add(this.transparentLabelEdits);
            this.Controls.Add(this.imageButtonEdits);
            this.Controls.Add(this.imageButtonQuantityDown);
            this.Controls.Add(this.imageButtonQuantityUp);
            this.Controls.Add(this.imageButtonRotate);
            this.Controls.Add(this.textFieldProduct);
            this.Controls.Add(this.textFieldQuantity);
            this.Controls.Add(this.imageBoxBackground);
            this.Name = "TN6ImageCell";
            this.Size = new System.Drawing.Size(214, 342);
            this.ResumeLayout(false);

        }
        #endregion

        #region Public API

        /// <summary>
        /// Background image for the edits button
        /// </summary>
        public string EditsButtonDatabaseKey
        {
            get { return _editsButtonDatabaseKey; }
            set
            {
                _editsButtonDatabaseKey = value;
                // Takes effect at once, whatever the expanded or video state.
                imageButtonEdits.DatabaseKey = _editsButtonDatabaseKey;
            }
        }

        /// <summary>
        /// Database key for the edits button label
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

        /// <summary>
        /// Background image used while expanded
        /// </summary>
        public string ExpandedBackgroundDatabaseKey
        {
            get { return _expandedBackgroundDatabaseKey; }
            // The new key reaches the background right away only while expanded.
            // ExpandedStateChanged also skips the background while the selection is minimized.
            set
            {
                _expandedBackgroundDatabaseKey = value;
                MediaSupport.Instance.GetBitmap(_expandedBackgroundDatabaseKey);
                if (_expanded)
                {
                    ExpandedStateChanged();
                }
            }
        }

        /// <summary>
        /// Background image used while not expanded
        /// </summary>
        public string RegularBackgroundDatabaseKey
        {
            get { return _regularBackgroundDatabaseKey; }
            set
            {
                _regularBackgroundDatabaseKey = value;
                // While expanded, the key is only stored, and the next collapse applies it and
                // resizes the cell to its bitmap.
                if (!_expanded)
                {
                    ExpandedStateChanged();
                }
            }
        }

        /// <summary>
        /// Selection icon shown when the quantity is above zero
        /// </summary>
        public string SelectionIconSelectedDatabaseKey
        {
            get { return _selectionIconSelectedDatabaseKey; }
            set
            {
                _selectionIconSelectedDatabaseKey = value;
                // While the quantity is zero, the key is only stored, and SetQuantityControls
                // applies it once the quantity rises above zero.
                if (_quantity > 0)
                {
                    imageBoxSelectionBox.DatabaseKey = _selectionIconSelectedDatabaseKey;
                }
            }
        }

        /// <summary>
        /// Selection icon shown when the quantity is zero
        /// </summary>
        public string SelectionIconNotSelectedDatabaseKey
        {
            get { return _selectionIconNotSelectedDatabaseKey; }
            set
            {
                _selectionIconNotSelectedDatabaseKey = value;
                // Applied at once only when the quantity is zero or below. Otherwise
                // SetQuantityControls uses it when the quantity drops back.
                if (_quantity <= 0)
                {
                    imageBoxSelectionBox.DatabaseKey = _selectionIconNotSelectedDatabaseKey;
                }
            }
        }

        /// <summary>
        /// Background image for the quantity field
        /// </summary>
        public string QuantityTextFieldDatabaseKey
        {
            get { return _quantityTextFieldDatabaseKey; }
            set
            {
                _quantityTextFieldDatabaseKey = value;
                textFieldQuantity.DatabaseKey = _quantityTextFieldDatabaseKey;
            }
        }

        /// <summary>
        /// Background image for the product field
        /// </summary>
        public string ProductTextFieldDatabaseKey
        {
            get { return _productTextFieldDatabaseKey; }
            set
            {
                _productTextFieldDatabaseKey = value;
                textFieldProduct.DatabaseKey = _productTextFieldDatabaseKey;
            }
        }

        /// <summary>
        /// Image for the warning glyph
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

        /// <summary>
        /// Controls Visibility of the Please Wait notifier label
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PleaseWaitVisible
        {
            set
            {
                // Write-only. Setting true restarts the delayed blink, and setting false hides the
                // label and tears down the timer.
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
        /// Toggle Mode property
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ToggleMode
        {
            get { return _toggleMode; }
            set
            {
                // Always relays out, even when the value is unchanged.
                _toggleMode = value;
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// Use alternate Product Text boolean property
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

        /// <summary>
        /// Alternate Product Text
        /// </summary>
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

        /// <summary>
        /// QuantityControlsVisible property
        /// Set to `true` to show the quantity controls along with the product text and edits button (expanded mode)
        /// Set to `false` to hide them, leaving just the image and small selection icon (when not expanded)
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool QuantityControlsVisible
        {
            get { return _quantityControlsVisible; }
            set
            {
                // False hides the quantity controls in expanded mode. It also makes
                // UpdateProductInfoField show the quantity-plus-product text even while expanded.
                _quantityControlsVisible = value;
                ExpandedStateChanged();
            }
        }
        /// <summary>
        /// CellIndex property
        /// Keeps track of this image cell's index in an instance array
        /// Not intended to be use by any UI code, just some control behind the scenes does this
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CellIndex
        {
            get { return _cellIndex; }
            set { _cellIndex = value; }
        }

        /// <summary>
        /// PictureVisible property
        /// Set to `true` to make the picture show
        /// Set to `false` to make the picture disappear, making it so you can't see it, replacing it with the ImageBox's background
        /// Most likely use case for this is controlling a list of image cells with a focus scroller
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PictureVisible
        {
            get { return _pictureVisible; }
            set
            {
                // Hiding the picture also disables the extract button, so a hidden cell cannot
                // start frame extraction. The glyph's own visibility is recomputed only by
                // VideoMode or ExpandedStateChanged.
                _pictureVisible = value;
                imaViewer.Visible = _pictureVisible;
                imageBoxVideoGlyph.RefreshBackground();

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

        /// <summary>
        /// Expanded property
        /// Set to `true` to make the image cell show the quantity controls along with the image and large selection icon
        /// Set to `false` to make the image cell show just the image without quantity controls and large selection icon, it is rendered smaller in this mode
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                // Skips the relayout when the value is unchanged. ToggleMode,
                // QuantityControlsVisible and MinimizedSelection relayout on every set.
                if (_expanded == value)
                {
                    return;
                }
                _expanded = value;
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// WarningVisible property
        /// Set to `true` to make this image cell to warn the user about an oversized image, which shows up underneath the image
        /// Set to `false` to hide the warning glyph
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WarningVisible
        {
            get { return _warningVisible; }
            set
            {
                // The glyph shows only on a selectable cell. Selectable re-evaluates the same
                // expression, so the two can be set in either order.
                _warningVisible = value;
                imageBoxWarning.Visible = _warningVisible && _selectable;
            }
        }
       
        /// <summary>
        /// Quantity property
        /// Sets and gets the quantity of prints to be created
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                // With MaximumQuantity 5, setting 8 stores 5 and raises QuantityChanged, while
                // setting 3 stores 3 and raises nothing. With -1 there is no upper bound, and
                // negative values are not rejected here.
                _quantity = value;
                if (_maximumQuantity != -1 && _quantity > _maximumQuantity)
                {
                    // Reduce our quantity to our max and raise an event if required.
                    _quantity = _maximumQuantity;
                    RaiseQuantityChanged();
                }

                // Runs on every set, so the text, buttons, icon and product field update even when
                // no clamp happened.
                SetQuantityControls();
            }
        }

        /// <summary>
        /// EditsButtonVisible property
        /// Controls the visibility of the Edits button and the static text label for it next to the image, when in expanded mode
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EditsButtonVisible
        {
            get { return _editsVisible; }
            set
            {
                _editsVisible = value;
                // While collapsed, only the field changes, and the expanded branch of
                // ExpandedStateChanged applies it later.
                if (Expanded)
                {
                    imageButtonEdits.Visible = _editsVisible;
                    transparentLabelEdits.Visible = _editsVisible;
                }
            }
        }

        /// <summary>
        /// ProductInfo property
        /// Sets and gets the product string
        /// Valid string inputs are anything that can feed into the media support object for finding text strings
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ProductInfo
        {
            // Returns the displayed text rather than the key in _productInfo. After setting a key,
            // the getter gives its resolved text, and in collapsed mode that text is combined with
            // the quantity.
            get { return textFieldProduct.Text; }
            set
            {
                _productInfo = value;
                UpdateProductInfoField();
            }
        }

        /// <summary>
        /// Filename property
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Filename
        {
            get { return transparentLabelFilename.Text; }
            set
            {
                // Keeps only the bare name, so a value such as C:\photos\img001.jpg displays as
                // img001.
                string fileName = Path.GetFileNameWithoutExtension(value);
                transparentLabelFilename.Text = fileName;
            }
        }

        /// <summary>
        /// ImageID property
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ImageID
        {
            get { return transparentLabelID.Text; }
            // Shares no storage with Filename or Title. The label's ImageChanged handler may also
            // change this text.
            set { transparentLabelID.Text = value; }
        }

        /// <summary>
        /// Picture property
        /// Render an image stored in a .NET Image class object
        /// In cases where this gets set, the Underlying Image member of the Ima Viewer will be returned null
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Picture
        {
            set
            {
                // Write-only. The image goes straight to the viewer as a pre-rendered source.
                imaViewer.PreRenderedImageSource = value;
            }
        }

        /// <summary>
        /// Selectable property
        /// Controls whether the cell can be selected and edited
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Selectable
        {
            get { return _selectable; }
            set
            {
                // Enables the edits button and sets the selection box and warning glyph together.
                // The quantity buttons are re-evaluated only at the next SetQuantityControls, when
                // Quantity or MaximumQuantity is set.
                _selectable = value;
                imageButtonEdits.Enabled = _selectable;
                imageBoxSelectionBox.Visible = _videoSelectable && _selectable;
                imageBoxWarning.Visible = _warningVisible && _selectable;
            }
        }

        /// <summary>
        /// MaximumQuantity property
        /// The largest quantity that may be selected for this cell
        /// </summary>
        /// <remarks> -1 is a special value for no maximum (like with Greeting Cards) </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MaximumQuantity
        {
            get { return _maximumQuantity; }
            set
            {
                // Lowering the cap below the current quantity clamps it. For example, quantity 4
                // with a new maximum of 2 becomes 2 and raises QuantityChanged, while -1 lifts the
                // cap without changing the quantity.
                _maximumQuantity = value;

                if (_maximumQuantity != -1 && _quantity > _maximumQuantity)
                {
                    // Reduce our quantity to our max and raise an event if required.
                    _quantity = _maximumQuantity;
                    RaiseQuantityChanged();
                }

                SetQuantityControls();
            }
        }


        /// <summary>
        /// Exposes the minimized selection box. Override this when you get the QuantityChaged event
        /// instead
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool MinimizedSelection
        {
            get { return _minimizedSelection; }
            set
            {
                // Always relays out. See the expanded branch of ExpandedStateChanged for the
                // controls it hides.
                _minimizedSelection = value;
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// Controls plugin designer and script id in test manager
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new string Name
        {
            set
            {
                // Outside the designer, the name is also copied into Text before base.Name is set.
                if (!DesignMode)
                {
                    this.Text = value;
                }
                base.Name = value;
            }
            get
            {
                return base.Name;
            }
        }

        /// <summary>
        /// Special mode for Video Image Cells. When in this mode a few additional things will happen.
        /// 1. Static text field "Extract" is displayed
        /// 2. Edit button ->> Extract Video Frames
        /// 3. Quantity controls disappear
        /// 4. Product Info text field disappears
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool VideoMode
        {
            get
            {
                return _videoMode;
            }
            set
            {
                // Only the selection box and glyph change here. The extract button, the labels and
                // the quantity controls follow the mode at the next ExpandedStateChanged call,
                // such as one made from ToggleMode or MinimizedSelection.
                _videoMode = value;
                imageBoxSelectionBox.Visible = !_videoMode;

                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                imageBoxVideoGlyph.RefreshBackground();
            }
        }

        /// <summary>
        /// Controls whether or not this is selectable. Unlike regular selectable this only controls the selection box.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool VideoSelectable
        {
            get
            {
                return _videoSelectable;
            }
            set
            {
                _videoSelectable = value;
                imageBoxSelectionBox.Visible = _videoSelectable;
            }
        }

        /// <summary>
        /// Video time length
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string VideoTime
        {

            get
            {
                return textFieldVideoTime.Text;
            }
            set
            {
                textFieldVideoTime.Text = value;

                // An empty time hides the time field and any other value shows it, so setting
                // VideoTime overrides an earlier ShowVideoTimeLabel.
                if (textFieldVideoTime.Text.Equals(""))
                {
                    ShowVideoTimeLabel = false;
                }
                else
                {
                    ShowVideoTimeLabel = true;
                }

            }
        }

        /// <summary>
        /// Controls the visibility of the product label, bypasses the default visibility that comes with quantity
        /// controls. Great for custom select layouts with few choices.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowProductLabel
        {
            get
            {
                return _showProductLabel;
            }
            set
            {
                // Sets visibility directly. The expanded branch of ExpandedStateChanged also
                // requires non-video, non-toggle and non-minimized, and the collapsed branch
                // ignores this flag.
                _showProductLabel = value;
                textFieldProduct.Visible = value;
            }
        }

        /// <summary>
        /// Controls the visibility of the video glyph.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowVideoGlyph
        {
            get { return _showVideoGlyph; }
            set
            {
                // Sets visibility directly, even outside VideoMode. VideoMode and
                // ExpandedStateChanged later recombine it with the mode and picture flags.
                _showVideoGlyph = value;
                imageBoxVideoGlyph.Visible = value;
            }
        }

        /// <summary>
        /// Controls the visibility of the video time label.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowVideoTimeLabel
        {
            get
            {
                return _showVideoTimeLabel;
            }
            set
            {
                // Applied directly. ExpandedStateChanged shows the field only in video mode.
                _showVideoTimeLabel = value;
                textFieldVideoTime.Visible = value;
            }
        }

        /// <summary>
        /// Controls the visibility of the frame.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowFrame
        {
            get { return imageBoxBackground.Visible; }
            set
            {
                // The getter reports the background's visibility. Turning the frame off also hides
                // the selection box and switches the ID label to the "default" text color, and
                // turning it on restores "ImageCell.ID".
                if (value)
                {
                    imageBoxBackground.Visible = true;
                    imageBoxSelectionBox.Visible = true;

                    transparentLabelID.TextColorKey = "ImageCell.ID";
                    transparentLabelID.RefreshBackground();
                }
                else
                {
                    imageBoxBackground.Visible = false;
                    imageBoxSelectionBox.Visible = false;

                    transparentLabelID.TextColorKey = "default";
                    transparentLabelID.RefreshBackground();
                }
            }
        }


        #endregion

        #region Helper Methods

        /// <summary>
        /// Shows the please wait notification
        /// </summary>
        private void ShowPleaseWaitNotification()
        {
            // The label is hidden and the interval reset to INITIAL_DELAY. A repeated show
            // therefore restarts the one-second wait instead of continuing a blink already in
            // progress.
            this.transparentLabelPleaseWait.Visible = false;
            if (_pleaseWaitTimer != null)
            {
                _pleaseWaitTimer.Stop();
            }
            // The timer is created once and reused while it lives, so the Tick handler is attached
            // only once per timer.
            if (_pleaseWaitTimer == null)
            {
                _pleaseWaitTimer = new Timer();
                _pleaseWaitTimer.Tick += new EventHandler(_pleaseWaitTimer_Tick);
            }
            _pleaseWaitTimer.Interval = INITIAL_DELAY;
            _pleaseWaitTimer.Start();
        }

        /// <summary>
        /// Hides the please wait notifier label
        /// </summary>
        private void HidePleaseWaitNotification()
        {
            // The label is hidden before the timer goes away, so a blink never stays stuck on. The
            // field is nulled so the Tick guard and the next show see that no timer is running.
            this.transparentLabelPleaseWait.Visible = false;
            if (_pleaseWaitTimer != null)
            {
                try
                {
                    _pleaseWaitTimer.Stop();
                    _pleaseWaitTimer.Tick -= new EventHandler(_pleaseWaitTimer_Tick);
                    _pleaseWaitTimer.Dispose();
                    _pleaseWaitTimer = null;
                }
                catch (System.NullReferenceException e)
                {
                    // Do nothing. Assume if disposed is null that we already disposed properly.
                    System.String temp = e.Message;
                }
            }
        }

        /// <summary>
        /// Updates the quantity controls with the correct text for the print quantity and ensures they are enabled
        /// or disabled based on the print quantity levels.
        /// </summary>
        private void SetQuantityControls()
        {
            // For example, quantity 3 with maximum 3 on a selectable cell shows "3", enables down,
            // disables up and selects the icon, while quantity 0 disables down and shows the
            // unselected icon.
            textFieldQuantity.Text = _quantity.ToString();
            // Down is enabled only on a selectable cell with a quantity above zero.
            imageButtonQuantityDown.Enabled = ((_quantity > 0) && (_selectable));
            // Up is enabled on a selectable cell while below the maximum, or with no maximum (-1).
            imageButtonQuantityUp.Enabled =
                ((_quantity < _maximumQuantity) || (_maximumQuantity == -1)) && (_selectable);

            // The icon tracks quantity alone: above zero selects it, and zero or below clears it.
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

        /// <summary>
        /// Updates the product info field with the correct text. When not expanded and with there are no quantity controls shown
        /// we display the quantity count, otherwise we give the product name.
        /// </summary>
        private void UpdateProductInfoField()
        {
            // Expanded with quantity controls shows just the resolved product text. Otherwise the
            // text comes from the "TN6ImageCell.QuantityProduct" substitution with the arguments
            // quantity and product, so quantity 2 and key "4x6" pass "2" and the text resolved for
            // "4x6".
            string productInfo = MediaSupport.Instance.GetTextString(_productInfo);
            if (_expanded && _quantityControlsVisible)
            {
                textFieldProduct.Text = productInfo;
            }
            else
            {
                string strQuantity = _quantity.ToString();
                textFieldProduct.Text = MediaSupport.Instance.GetTextStringSubst("TN6ImageCell.QuantityProduct", new string[] { strQuantity, productInfo });
            }
        }

        /// <summary>
        /// Raises the quantity changed event to any external objects
        /// </summary>
        private void RaiseQuantityChanged()
        {
            // Handlers receive this cell as sender and a null EventArgs, so they must not read e.
            if (QuantityChanged != null)
            {
                QuantityChanged(this, null);
            }
        }

        /// <summary>
        /// Raises the Edits button clicked event
        /// </summary>
        private void RaiseEditsButtonClicked()
        {
            // A non-selectable cell swallows the click without notifying anyone.
            if (this.Selectable == false)
            {
                return;
            }

            if (EditsButtonClicked != null)
            {
                EditsButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Raises the Extract Video Button Clicked event
        /// </summary>
        private void RaiseExtractVideoButtonClicked()
        {
            if (this.Selectable == false)
            {
                return;
            }

            if (ExtractVideoButtonClicked != null)
            {
                ExtractVideoButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Raises the Rotate Button Clicked event
        /// </summary>
        private void RaiseRotateButtonClicked()
        {
            if (this.Selectable == false)
            {
                return;
            }

            if (RotateButtonClicked != null)
            {
                RotateButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Raises the image cell touched event
        /// </summary>
        private void RaiseImageCellTouched()
        {
            if (this.Selectable == false)
            {
                return;
            }

            if (ImageCellTouched != null)
            {
                ImageCellTouched(this, null);
            }
        }

        /// <summary>
        /// Handles what happens when the user switches states between expanded/not
        /// </summary>
        private void ExpandedStateChanged()
        {
            // Each child's visibility is recomputed from the flags. The RefreshBackground calls
            // then repaint the overlaid labels and icons, and UpdateProductInfoField switches the
            // product text between its two forms.
            if (_expanded)
            {
                if (!_minimizedSelection)
                {
                    imageBoxBackground.DatabaseKey = _expandedBackgroundDatabaseKey;
                    // The cell's size follows the loaded bitmap, so a background key change can
                    // resize the whole control.
                    imageBoxBackground.Size = imageBoxBackground.LoadedImage.Size;
                    this.Size = imageBoxBackground.Size;
                }
                // The quantity field and both buttons show only when not in video, toggle or
                // minimized mode and when QuantityControlsVisible is true.
                textFieldQuantity.Visible = !_videoMode && !_toggleMode && _quantityControlsVisible && !_minimizedSelection;
                imageButtonQuantityUp.Visible = !_videoMode && !_toggleMode && _quantityControlsVisible && !_minimizedSelection;
                imageButtonQuantityDown.Visible = !_videoMode && !_toggleMode && _quantityControlsVisible && !_minimizedSelection;
                textFieldProduct.Visible = !_videoMode && !_toggleMode && !_minimizedSelection && _showProductLabel;
                // The edits button ignores video mode while its label does not. The extract button
                // sits in the same rectangle and was added to Controls earlier, so it lies in
                // front when both are visible.
                imageButtonEdits.Visible = _editsVisible && !_minimizedSelection;
                transparentLabelEdits.Visible = !_videoMode && _editsVisible && !_minimizedSelection;
                // Rotate replaces the quantity controls in toggle mode, but not in video mode.
                imageButtonRotate.Visible = !_videoMode && _toggleMode && !_minimizedSelection;
                transparentLabelRotate.Visible = !_videoMode && _toggleMode && !_minimizedSelection;

                transparentLabelExtractVideo.Visible = _videoMode;
                imageButtonExtractVideo.Visible = _videoMode;

                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                textFieldVideoTime.Visible = _videoMode && _showVideoTimeLabel;

                // The overlaid controls are repainted after the visibility changes so their
                // backgrounds match the new layout.
                transparentLabelFilename.RefreshBackground();
                transparentLabelID.RefreshBackground();
                imageBoxSelectionBox.RefreshBackground();
                textFieldProduct.RefreshBackground();
                transparentLabelExtractVideo.RefreshBackground();

                imageBoxVideoGlyph.RefreshBackground();

                UpdateProductInfoField();
            }
            else
            {
                // The collapsed layout always uses the regular background and hides the quantity,
                // edits, rotate and extract buttons. The video glyph, extract label and time field
                // still follow video mode.
                imageBoxBackground.DatabaseKey = _regularBackgroundDatabaseKey;
                imageBoxBackground.Size = imageBoxBackground.LoadedImage.Size;
                this.Size = imageBoxBackground.Size;
                textFieldQuantity.Visible = false;
                imageButtonQuantityUp.Visible = false;
                imageButtonQuantityDown.Visible = false;
                imageButtonEdits.Visible = false;
                transparentLabelEdits.Visible = false;
                imageButtonRotate.Visible = false;
                transparentLabelRotate.Visible = false;
                imageButtonExtractVideo.Visible = false;

                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                transparentLabelExtractVideo.Visible = _videoMode;
                textFieldVideoTime.Visible = _videoMode && _showVideoTimeLabel;

                // While collapsed, the product field shows the quantity-plus-product text unless
                // toggle or video mode is on.
                textFieldProduct.Visible = !_toggleMode && !_videoMode;

                transparentLabelFilename.RefreshBackground();
                transparentLabelID.RefreshBackground();
                imageBoxSelectionBox.RefreshBackground();
                textFieldProduct.RefreshBackground();

                imageBoxVideoGlyph.RefreshBackground();

                UpdateProductInfoField();
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event that handles the increment increase button being pressed
        /// </summary>
        private void imageButtonQuantityUp_Click(object sender, EventArgs e)
        {
            // For example, with initial 1, increment 1 and maximum 3, successive presses give 1, 2
            // and then 3. With initial 5, the first press jumps from 0 to 5, and the setter clamps
            // any overshoot of the maximum.
            if (this.Quantity == 0)
                Quantity = _initialQuantity;
            else
                Quantity = Quantity + _incrementQuantity;

            // Reaching the maximum raises QuantityChanged here as well as on MouseUp. During
            // auto-repeat, listeners therefore hear about the limit before the button is released.
            if (Quantity == _maximumQuantity)
            {
                RaiseQuantityChanged();
            }
        }

        /// <summary>
        /// Event that handles the increment decrease button being pressed
        /// </summary>
        private void imageButtonQuantityDown_Click(object sender, EventArgs e)
        {
            // Steps below the initial quantity drop to zero. For example, with initial 5 and
            // increment 1, quantity 5 goes to 4 and then to 0, and with initial 1, quantity 1 goes
            // to 0.
            Quantity = Quantity - _incrementQuantity;
            if (Quantity < _initialQuantity)
                Quantity = 0;

            // Reaching zero notifies at once, in addition to the MouseUp raise.
            if (Quantity == 0)
            {
                RaiseQuantityChanged();
            }

        }

        /// <summary>
        /// Event that handles the alter button being pressed
        /// </summary>
        private void imageButtonEdits_Click(object sender, EventArgs e)
        {
            // The Selectable check lives in RaiseEditsButtonClicked.
            RaiseEditsButtonClicked();
        }

        /// <summary>
        /// Event that handles the extract video button being pressed
        /// </summary>
        private void imageButtonExtractVideo_Click(object sender, EventArgs e)
        {
            // Gated by Selectable in RaiseExtractVideoButtonClicked.
            RaiseExtractVideoButtonClicked();
        }

        /// <summary>
        /// Event that handles the rotate button being pressed
        /// </summary>
        private void imageButtonRotate_Click(object sender, EventArgs e)
        {
            // Gated by Selectable in RaiseRotateButtonClicked.
            RaiseRotateButtonClicked();
        }

        /// <summary>
        /// Event that handles the any of the Image Viewer being touched
        /// </summary>
        private void imaViewer_Click(object sender, EventArgs e)
        {
            // Shared by the click and double-click events of most child controls, so a
            // double-click raises ImageCellTouched for each click it delivers.
            RaiseImageCellTouched();
        }

        /// <summary>
        /// Timer Tick handler for Please Wait notification blinking
        /// </summary>
        private void _pleaseWaitTimer_Tick(object sender, EventArgs e)
        {
            // Added this check because the Hide message from 
            // FrmCustomSelect can lead to a disposed _pleaseWaitTimer
            // when the tick event arrives at a later time
            if (_pleaseWaitTimer == null)
            {
                // A Tick already queued can arrive after HidePleaseWaitNotification has released
                // the timer, and it is dropped here.
                return;
            }

            try
            {
                // Only the first tick still has INITIAL_DELAY as its interval, and it switches to
                // the faster blink. Each tick, including the first, toggles the label.
                if (_pleaseWaitTimer.Interval == INITIAL_DELAY)
                {
                    _pleaseWaitTimer.Interval = BLINK_DELAY;
                }
                this.transparentLabelPleaseWait.Visible = !this.transparentLabelPleaseWait.Visible;
            }
            catch (System.NullReferenceException ne)
            {
                // The exception is swallowed only when the timer was cleared during the tick.
                // Otherwise it is rethrown.
                if (_pleaseWaitTimer != null)
                {
                    throw ne;
                }
            }
        }

        /// <summary>
        /// Event handler for the quantity up button mouse up
        /// </summary>
        private void imageButtonQuantityUp_MouseUp(object sender, MouseEventArgs e)
        {
            // One notification per release, however many AutoClick steps ran while the button was
            // held.
            RaiseQuantityChanged();
        }

        /// <summary>
        /// Event handler for the quantity down button mouse up
        /// </summary>

        private void imageButtonQuantityDown_MouseUp(object sender, MouseEventArgs e)
        {
            RaiseQuantityChanged();
        }

        #endregion

        #region ITopLevelKioskWindow Members

        /// <summary>
        /// Reads and writes the same label as Filename, but the setter stores the value as given
        /// without stripping the path or extension.
        /// </summary>
        public string Title
        {
            get
            {
                return transparentLabelFilename.Text;
            }
            set
            {
                transparentLabelFilename.Text = value;
            }
        }

        #endregion

        /// <summary>
        /// Initial Quantity property
        /// </summary>        
        public int InitialQuantity
        {
            // A plain field with no validation. It is read by both quantity button handlers.
            get { return _initialQuantity; }
            set { _initialQuantity = value; }
        }

        /// <summary>
        /// Increment Quantity property
        /// </summary>        
        public int IncrementQuantity
        {
            // A plain field with no validation. Zero would stop the up button from advancing past
            // the initial quantity.
            get { return _incrementQuantity; }
            set { _incrementQuantity = value; }
        }

        /// <summary>
        /// Explicit implementation that forwards to the control's own Visible, bypassing every
        /// visibility flag of the cell.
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

        /// <summary>
        /// Forwards to Control.Update, which repaints invalidated areas immediately.
        /// </summary>
        void IBatchSelectionImageCell.Update()
        {
            base.Update();
        }

    }

}
